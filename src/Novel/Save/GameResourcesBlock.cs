/*
 * Serializable save block that declares no fields.
 */
using System;

[Serializable]
public class GameResourcesBlock
{
}
