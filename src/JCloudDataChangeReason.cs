/**
 * @brief Reason why the key-value data was changed by cloud.
 *
 * On some platforms additional reasons such as "out of cloud quota" or "next user logged in" can appear.
 */
public enum JCloudDataChangeReason
{
    /**
     * @brief Means that the remote update were received from the cloud storage.
     *
     * On iOS also could appear when user for some reason changes account for on-device settings.
     */
    JCloudDataServerChange,

    /**
     * @brief Can appear first time when user performs initial sync with cloud.
     */
    JCloudDataInitialSyncChange,

    /**
     * @brief Indicates that user uploaded too much data and cloud storage cannot accept any more.
     *
     * When this value appear the data will not be synchronized with cloud.
     */
    JCloudDataQuotaViolationChange,

    /**
     * @brief On iOS can appear when user logges in as another user on iCloud for on device settings.
     */
    JCloudDataAccountChange
}
