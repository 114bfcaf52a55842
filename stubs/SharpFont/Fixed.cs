// Stand-in for SharpFont (a FreeType binding): FreeType's fixed-point numbers, 26.6 (positions, sizes) and 16.16 (advances).
namespace SharpFont
{
    public struct Fixed26Dot6
    {
        private Fixed26Dot6(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public static Fixed26Dot6 FromRawValue(int value) => new Fixed26Dot6(value);

        public double ToDouble() => Value / 64.0;

        public static explicit operator Fixed26Dot6(double value) => new Fixed26Dot6((int)System.Math.Round(value * 64.0));

        public static explicit operator double(Fixed26Dot6 value) => value.ToDouble();

        public static Fixed26Dot6 operator -(Fixed26Dot6 left, Fixed26Dot6 right) => new Fixed26Dot6(left.Value - right.Value);
    }

    public struct Fixed16Dot16
    {
        private Fixed16Dot16(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public static Fixed16Dot16 FromRawValue(int value) => new Fixed16Dot16(value);

        public double ToDouble() => Value / 65536.0;
    }
}
