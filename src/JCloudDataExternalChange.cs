using System;

/// <summary>
/// Cloud update; ChangedKeyValues is null in a default instance.
/// </summary>
public struct JCloudDataExternalChange
{
    /**
     * @brief Reason that data was changed.
     */
    public JCloudDataChangeReason Reason;
    
    /**
     * @brief Array of changed key-value pairs.
     */
    public JCloudKeyValueChange[] ChangedKeyValues;
}
