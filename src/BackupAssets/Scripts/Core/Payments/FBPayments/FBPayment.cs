/// <summary>
/// One Facebook payment id with its mutable processing status.
/// </summary>
public class FBPayment
{
    public FBPayment(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }

    public FBPaymentStatus Status { get; set; }
}
