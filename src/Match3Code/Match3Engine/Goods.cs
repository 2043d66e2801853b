/*
 * Goods is an empty base class, and its subclasses only hold public fields with quantities of
 * granted extras. Nothing in this code reads or applies them.
 */
namespace Match3Engine
{
public class Goods
{
	public Goods()
	{
	}
}

public class ExtraMoves : Goods
{
	public int Count;
}

public class ExtraTime : Goods
{
	public int Count;
}
public class ExtraBundle : Goods
{
	public int MovesCount;
	public float TimeAdd;
	public int BombLineCount;
	public int BombCrossCount;
	public int TornadoCount;
	public int LassoCount;
	public int TimerBombMoves;
}
public class ReturnLizards : Goods
{
	public int Count;
}
}
