// Stands in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): values that convert to and from their plain types; the value is kept as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;

        public static implicit operator ObscuredInt(int value)
        {
            ObscuredInt obscured;
            obscured.value = value;
            return obscured;
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        private float value;

        public static implicit operator ObscuredFloat(float value)
        {
            ObscuredFloat obscured;
            obscured.value = value;
            return obscured;
        }

        public static implicit operator float(ObscuredFloat obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    [Serializable]
    public struct ObscuredBool
    {
        private bool value;

        public static implicit operator ObscuredBool(bool value)
        {
            ObscuredBool obscured;
            obscured.value = value;
            return obscured;
        }

        public static implicit operator bool(ObscuredBool obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
