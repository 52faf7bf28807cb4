namespace TeldaTia
{
    /// <summary>
    /// The screen the update window shows. ShowFrame sets the panels and buttons from this value.
    /// </summary>
    public enum Frame
    {
        Checking,
        DownloadingSetup,
        InstallUpdates,
        UpdatedSuccessfully,
        AlreadyUpToDate,
        UpdateInfo,
        Error
    }
}
