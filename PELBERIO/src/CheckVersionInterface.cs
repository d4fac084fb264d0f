namespace PELBERIO
{
    /// <summary>
    /// Versions are exchanged as strings; comparing them is left to implementers.
    /// </summary>
    public interface CheckVersionInterface
    {
        /// <summary>
        /// 取得當前APP安裝版本
        /// </summary>
        string GetCurrentAppVersion();

        /// <summary>
        /// 取得市集上的最新版本版號    
        /// </summary>
        string GetLatestAppVersionFromOnlineStore();

        /// <summary>
        /// 檢查目前裝置上是否有新版本 
        /// </summary>
        bool HaveNewerAppVersionFromOnlineStore();
    }
}
