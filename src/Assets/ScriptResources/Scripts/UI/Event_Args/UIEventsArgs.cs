/// <summary>
/// UI event argument types: a base holding the event type, and subclasses carrying a value, a mail
/// id or a count.
/// </summary>
public class UIEventsArgs
{
    public UIEventType eventType;
}

public class UIEventsValueChangedArgs : UIEventsArgs
{
    public int newValue { get; set; }
}

public class UIEventsMailsArgs : UIEventsArgs
{
    public string MailId { get; set; }
}

public class UIEventsMessagesArgs : UIEventsArgs
{
    public int count;
}
