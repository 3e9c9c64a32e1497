/**
 * @brief Change type that was applied to the document by cloud synchronization.
 */
public enum JCloudDocumentChangeType
{
    /**
     * @brief The document has just been added to cloud storage.
     */
    Added = 0,
    
    /**
     * @brief The document has been changed in the cloud storage.
     */
    Changed,
    
    /**
     * @brief The document has been removed from cloud storage.
     */
    Removed
}
