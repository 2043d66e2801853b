/*
 * Serializable roulette save block that declares no fields.
 */
using System;

[Serializable]
public class RouletteBlock
{
}
