/**
 * @brief Types of key-value pairs stored in key-value cloud storage.
 */
public enum JCloudDataValueType
{
    /**
     * @brief There is no key in storage with a given key.
     */
    JCloudDataNull = 0,

    /**
     * @brief A value is a 32-bit signed integer.
     */
    JCloudDataInt,

    /**
     * @brief A value is a 64-bit double floating point number.
     */
    JCloudDataFloat,

    /**
     * @brief A value is a UTF-8 encoded string.
     */
    JCloudDataString
}
