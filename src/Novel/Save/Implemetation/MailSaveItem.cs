/*
 * Serializable record of a mail item, identified only by its name.
 */
using System;

[Serializable]
public class MailSaveItem
{
    public string Name;
}
