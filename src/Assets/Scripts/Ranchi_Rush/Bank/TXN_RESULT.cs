/// <summary>
/// Outcome of a purchase transaction, from Pending to Error.
/// </summary>
public enum TXN_RESULT
{
    Pending,
    Authorized,
    Refused,
    Canceled,
    Error
}
