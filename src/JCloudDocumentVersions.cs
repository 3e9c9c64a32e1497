using System;

/// <summary>
/// Version list and hash; array null when default.
/// </summary>
public struct JCloudDocumentVersions
{
    /**
     * @brief String hash of the versions array, used for comparison.
     */
    public string versionsHash;
    
    /**
     * @brief Versions metadata. Indexed from latest to earlier.
     */
    public JCloudDocumentVersionMetadata[] versionsMetadata;
}
