using System;

/**
 * @brief Struct represents a single difference between key-value storage value on cloud and on device.
 *
 * Contains a key, old and new values together with their types.
 */
public struct JCloudKeyValueChange
{
    /**
     * @brief Changed key.
     */
    public string Key;

    /**
     * @brief Type of the old value. Is one of `JCloudDataNull`, `JCloudDataInt`, `JCloudDataFloat`, `JCloudDataString`.
     */
    public JCloudDataValueType OldValueType;
    
    /**
     * @brief Old value. Value type depends on `old_value_type`.
     */
    public object OldValue;
    
    /**
     * @brief Type of the new value. Is one of `JCloudDataNull`, `JCloudDataInt`, `JCloudDataFloat`, `JCloudDataString`.
     */
    public JCloudDataValueType NewValueType;
    
    /**
     * @brief New value. Value type depends on `new_value_type`.
     */
    public object NewValue;
}
