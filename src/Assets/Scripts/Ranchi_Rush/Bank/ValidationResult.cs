/// <summary>
/// Result of a validation; Test and SuccessTest share one value.
/// </summary>
public enum ValidationResult
{
    Success,
    SuccessTest,
    Test = SuccessTest,
    Failed,
    Error
}
