using System.IO;

/**
 * @brief Struct represents a set of changes applied to document by cloud on external system event.
 *
 * Can be placed into event instance of JCloudDocument.CloudEvent delegate.
 */
public struct JCloudDocumentExternalChange
{
    /**
     * @brief Path to the file on local file system which has changed.
     */
    public string path;

    /**
     * @brief Type of change that has ocured.
     */
    public JCloudDocumentChangeType change;
}
