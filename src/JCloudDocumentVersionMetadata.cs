using System;

/// <summary>
/// Version entry; default has null identifier and unset date.
/// </summary>
public struct JCloudDocumentVersionMetadata
{
    /**
     * @brief Version unique indentifier. Must never be changed because of being used for comparison.
     */
    public byte[] uniqueIdentifier;
    
    /**
     * @brief Modification date.
     */
    public DateTime modificationDate;
    
    /**
     * @brief Indicated if this version is current.
     */
    public bool isCurrent;
}
