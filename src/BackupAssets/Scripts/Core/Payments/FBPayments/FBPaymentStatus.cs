/// <summary>
/// A payment's state: consumed on the client, waiting for the server, or consumed on the server.
/// </summary>
public enum FBPaymentStatus
{
    ConsumedOnClient,
    WaitingForServer,
    ConsumedOnServer
}
