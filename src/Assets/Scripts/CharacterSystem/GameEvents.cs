/*
 * Typed game event handler delegate and its arguments: a base, an old/new value pair and a mail
 * id.
 */
using System;

public delegate void GameEventDelegate<T>(T args) where T : GameEventArgs;

public class GameEventArgs : EventArgs
{
}

public class ValueChangedArgs<T> : GameEventArgs
{
    public T Old;
    public T New;
}

public class MailEventArgs : GameEventArgs
{
    public string MailId;
}
