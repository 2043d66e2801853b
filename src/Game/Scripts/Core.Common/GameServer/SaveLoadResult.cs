/// <summary>
/// Pairs a save-load response with an error flag for the load.
/// </summary>
public class SaveLoadResult
{
    public bool error;
    public SaveLoadRespDTO response;
}
