using System;

/**
 * @brief A set of possible error results when working with JCloudDocument.
 */
public enum JCloudDocumentError
{
    /**
     * @brief Document-agnostic error related to cloud plugin.
     *
     * Do not rely on this value because there may be more plugin errors added in the future.
     */
    PluginError,

    /**
     * @brief Invalid arguments provided to JCloudDocument method.
     */
    InvalidArguments,

    /**
     * @brief Document on specified path was not found.
     */
    DocumentNotFound,

    /**
     * @brief Document save failed because document was changed on cloud.
     *
     * Usually returned when saving the document in conflict state. This indicates that some other
     * client has changed the document and user needs to resolve conflict between versions.
     * Adding new version identifier to a document also does not change document's metadata until
     * some new version is loaded.
     */
    OverwriteError,

    /**
     * @brief Error indicating that cloud document API returned error.
     */
    NativeError,

    /**
     * @brief Cloud document API signaled that cloud is unavalable.
     *
     * This error is typically returned when remote user is not logged-in.
     */
    CloudUnavailable,

    /**
     * @brief Version identifier in specified JCloudDocumentVersions is invalid.
     */
    InvalidVersionIdentifier,

    /**
     * @brief Version hash in JCloudDocumentVersions array is invalid.
     */
    InvalidVersionsHash,

    /**
     * @brief Downloading document from the cloud timed out.
     */
    DownloadTimeout,

    /**
     * @brief Current platform does not support opening documents represented by a current object.
     */
    InvalidPlatform,

    /**
     * @brief Sync error occured between device and cloud.
     */
    SyncError
}
