/**
 * A set of possible states of a JCloudDocument instance.
 */
public enum JCloudDocumentState
{
    /**
     * JCloudDocument is closed. Use Open to open it.
     */
    JCloudDocumentStateClosed = 0,

    /**
     * JCloudDocument is being opened.
     */
    JCloudDocumentStateOpening,

    /**
     * JCloudDocument is opened in normal state, no conflicts.
     */
    JCloudDocumentStateNormal,
    
    /**
     * JCloudDocument is opened and in state of conflict. Manual conflict resolution is required.
     */
    JCloudDocumentStateInConflict,
    
    /**
     * JCloudDocument is opened in editing disabled state. Modifications of and saves to the
     * document are not allowed.
     */
    JCloudDocumentStateEditingDisabled
}
