// Stand-in for the anti-cheat package's obscured value types: ObscuredInt, ObscuredFloat, ObscuredBool,
// ObscuredShort, ObscuredLong, ObscuredByte and ObscuredString. They hold their plain value (no encryption),
// convert implicitly to and from it, compare and hash by value, and are [Serializable] for BinaryFormatter.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int value;

        public ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public static ObscuredInt operator ++(ObscuredInt input) { input.value++; return input; }
        public static ObscuredInt operator --(ObscuredInt input) { input.value--; return input; }

        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.value == b.value; }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.value != b.value; }

        public bool Equals(ObscuredInt other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private float value;

        public ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public static ObscuredFloat operator --(ObscuredFloat input) { input.value--; return input; }

        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredShort : IEquatable<ObscuredShort>
    {
        private short value;

        public ObscuredShort(short value) { this.value = value; }

        public static implicit operator ObscuredShort(short value) { return new ObscuredShort(value); }
        public static implicit operator short(ObscuredShort value) { return value.value; }

        public static ObscuredShort operator ++(ObscuredShort input) { input.value++; return input; }
        public static ObscuredShort operator --(ObscuredShort input) { input.value--; return input; }

        public static bool operator ==(ObscuredShort a, ObscuredShort b) { return a.value == b.value; }
        public static bool operator !=(ObscuredShort a, ObscuredShort b) { return a.value != b.value; }

        public bool Equals(ObscuredShort other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredShort other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long value;

        public ObscuredLong(long value) { this.value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }

        public static ObscuredLong operator ++(ObscuredLong input) { input.value++; return input; }
        public static ObscuredLong operator --(ObscuredLong input) { input.value--; return input; }

        public static bool operator ==(ObscuredLong a, ObscuredLong b) { return a.value == b.value; }
        public static bool operator !=(ObscuredLong a, ObscuredLong b) { return a.value != b.value; }

        public bool Equals(ObscuredLong other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredLong other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredByte : IEquatable<ObscuredByte>
    {
        private byte value;

        public ObscuredByte(byte value) { this.value = value; }

        public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }
        public static implicit operator byte(ObscuredByte value) { return value.value; }

        public static ObscuredByte operator ++(ObscuredByte input) { input.value++; return input; }
        public static ObscuredByte operator --(ObscuredByte input) { input.value--; return input; }

        public static bool operator ==(ObscuredByte a, ObscuredByte b) { return a.value == b.value; }
        public static bool operator !=(ObscuredByte a, ObscuredByte b) { return a.value != b.value; }

        public bool Equals(ObscuredByte other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredByte other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool value;

        public ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public static bool operator ==(ObscuredBool a, ObscuredBool b) { return a.value == b.value; }
        public static bool operator !=(ObscuredBool a, ObscuredBool b) { return a.value != b.value; }

        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private string value;

        public ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value?.value; }

        public bool Equals(ObscuredString other) { return other is not null && string.Equals(value, other.value); }
        public override bool Equals(object obj) { return obj is ObscuredString other ? Equals(other) : obj is string s && string.Equals(value, s); }
        public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }

        public override string ToString() { return value; }
    }
}
