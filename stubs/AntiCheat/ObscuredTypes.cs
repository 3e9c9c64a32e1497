// Stand-in for Anti-Cheat Toolkit's ObscuredInt and ObscuredFloat: plain value holders (nothing is
// encrypted) with implicit conversions both ways, ++/-- on ObscuredInt, and JSON as plain numbers.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// Held as given. Anti-Cheat Toolkit's ObscuredInt instead keeps only an encrypted form and
        /// its crypto key, and decrypts it on each read.
        /// </summary>
        private int value;

        public ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.value;
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.value - 1);
        }

        public bool Equals(ObscuredInt other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        /// <summary>
        /// Held as given. The toolkit's ObscuredFloat instead keeps the float's bits encrypted
        /// under a crypto key.
        /// </summary>
        private float value;

        public ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return value.Equals(other.value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }

    /// <summary>Reads and writes ObscuredInt and ObscuredFloat as plain JSON numbers.</summary>
    public sealed class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(ObscuredInt) || type == typeof(ObscuredFloat);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt)
            {
                writer.WriteValue((int)(ObscuredInt)value);
            }
            else if (value is ObscuredFloat)
            {
                writer.WriteValue((float)(ObscuredFloat)value);
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type type = Nullable.GetUnderlyingType(objectType);
            if (reader.TokenType == JsonToken.Null)
            {
                return type != null ? null : Activator.CreateInstance(objectType);
            }
            type = type ?? objectType;
            if (type == typeof(ObscuredInt))
            {
                return (ObscuredInt)Convert.ToInt32(reader.Value, CultureInfo.InvariantCulture);
            }
            return (ObscuredFloat)Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
