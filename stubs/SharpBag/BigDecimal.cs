// Replaces SharpBag.Math.BigDecimal (an outside arbitrary-precision library that no package
// registry serves): the game's money, hit points and damage. A value is an unscaled
// System.Numerics.BigInteger and a count of digits after the point. Results keep at most
// MaxScale digits after the point (cut toward zero), so division and repeated products of
// fractions stay bounded. ToString() gives plain decimal digits ("12345", "-12.5": no exponent,
// no trailing zeros after the point), which Parse2/ParseExponent read back unchanged.
using System;
using System.Globalization;
using System.Numerics;

namespace SharpBag.Math
{
	public struct BigDecimal : IComparable, IComparable<BigDecimal>, IEquatable<BigDecimal>
	{
		const int MaxScale = 30;

		public static readonly BigDecimal ONE = new BigDecimal(BigInteger.One, 0);

		// value = m_iUnscaled / 10^m_iScale; kept without trailing zeros after the point.
		readonly BigInteger m_iUnscaled;
		readonly int m_iScale;

		BigDecimal(BigInteger iUnscaled, int iScale)
		{
			if (iScale > MaxScale)
			{
				iUnscaled /= BigInteger.Pow(10, iScale - MaxScale);
				iScale = MaxScale;
			}
			while (iScale > 0 && !iUnscaled.IsZero && (iUnscaled % 10).IsZero)
			{
				iUnscaled /= 10;
				--iScale;
			}
			if (iUnscaled.IsZero)
				iScale = 0;
			m_iUnscaled = iUnscaled;
			m_iScale = iScale;
		}

		public BigDecimal(long lValue) : this(new BigInteger(lValue), 0) { }
		public BigDecimal(decimal mValue) : this(Parse2(mValue.ToString(CultureInfo.InvariantCulture))) { }
		// Floats and doubles are taken by their shortest round-trip text, so 0.05f is 0.05.
		public BigDecimal(float fValue) : this(Parse2(fValue.ToString("R", CultureInfo.InvariantCulture))) { }
		public BigDecimal(double dValue) : this(Parse2(dValue.ToString("R", CultureInfo.InvariantCulture))) { }
		public BigDecimal(BigDecimal mValue)
		{
			m_iUnscaled = mValue.m_iUnscaled;
			m_iScale = mValue.m_iScale;
		}

		/// <summary>Reads "-12.5", "1500", "1.5E+20", "3e-2"; null or blank reads as 0.</summary>
		public static BigDecimal ParseExponent(string strValue)
		{
			if (string.IsNullOrWhiteSpace(strValue))
				return new BigDecimal();
			string s = strValue.Trim();
			int iExp = 0;
			int iE = s.IndexOfAny(new[] { 'e', 'E' });
			if (iE >= 0)
			{
				iExp = int.Parse(s.Substring(iE + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
				s = s.Substring(0, iE);
			}
			bool bNeg = s.StartsWith("-");
			if (bNeg || s.StartsWith("+"))
				s = s.Substring(1);
			int iDot = s.IndexOf('.');
			string strDigits = iDot < 0 ? s : s.Remove(iDot, 1);
			foreach (char c in strDigits)
			{
				if (c < '0' || c > '9')	// a second point lands here too
					throw new FormatException("BigDecimal: not a number: " + strValue);
			}
			if (strDigits.Length == 0)
				throw new FormatException("BigDecimal: not a number: " + strValue);
			BigInteger iUnscaled = BigInteger.Parse(strDigits, NumberStyles.None, CultureInfo.InvariantCulture);
			if (bNeg)
				iUnscaled = -iUnscaled;
			int iScale = (iDot < 0 ? 0 : s.Length - iDot - 1) - iExp;
			if (iScale < 0)
			{
				iUnscaled *= BigInteger.Pow(10, -iScale);
				iScale = 0;
			}
			return new BigDecimal(iUnscaled, iScale);
		}

		/// <summary>Same reading as ParseExponent (the table columns use both names).</summary>
		public static BigDecimal Parse2(string strValue)
		{
			return ParseExponent(strValue);
		}

		public static BigDecimal Pow(BigDecimal mBase, int iExponent)
		{
			if (iExponent < 0)
				return ONE / Pow(mBase, -iExponent);
			BigDecimal mResult = ONE;
			for (int i = 0; i < iExponent; ++i)
				mResult *= mBase;
			return mResult;
		}

		// Brings both values to the same scale.
		static void Align(BigDecimal a, BigDecimal b, out BigInteger ia, out BigInteger ib, out int iScale)
		{
			iScale = System.Math.Max(a.m_iScale, b.m_iScale);
			ia = a.m_iUnscaled * BigInteger.Pow(10, iScale - a.m_iScale);
			ib = b.m_iUnscaled * BigInteger.Pow(10, iScale - b.m_iScale);
		}

		public static BigDecimal operator +(BigDecimal a, BigDecimal b)
		{
			Align(a, b, out BigInteger ia, out BigInteger ib, out int iScale);
			return new BigDecimal(ia + ib, iScale);
		}

		public static BigDecimal operator -(BigDecimal a, BigDecimal b)
		{
			Align(a, b, out BigInteger ia, out BigInteger ib, out int iScale);
			return new BigDecimal(ia - ib, iScale);
		}

		public static BigDecimal operator -(BigDecimal a)
		{
			return new BigDecimal(-a.m_iUnscaled, a.m_iScale);
		}

		public static BigDecimal operator *(BigDecimal a, BigDecimal b)
		{
			return new BigDecimal(a.m_iUnscaled * b.m_iUnscaled, a.m_iScale + b.m_iScale);
		}

		public static BigDecimal operator /(BigDecimal a, BigDecimal b)
		{
			if (b.m_iUnscaled.IsZero)
				throw new DivideByZeroException();
			// a/b = (ua / ub) * 10^(sb - sa); computed with MaxScale digits after the point.
			BigInteger iNum = a.m_iUnscaled * BigInteger.Pow(10, MaxScale + b.m_iScale);
			return new BigDecimal(iNum / b.m_iUnscaled, MaxScale + a.m_iScale);
		}

		public static bool operator ==(BigDecimal a, BigDecimal b) { return a.CompareTo(b) == 0; }
		public static bool operator !=(BigDecimal a, BigDecimal b) { return a.CompareTo(b) != 0; }
		public static bool operator <(BigDecimal a, BigDecimal b) { return a.CompareTo(b) < 0; }
		public static bool operator >(BigDecimal a, BigDecimal b) { return a.CompareTo(b) > 0; }
		public static bool operator <=(BigDecimal a, BigDecimal b) { return a.CompareTo(b) <= 0; }
		public static bool operator >=(BigDecimal a, BigDecimal b) { return a.CompareTo(b) >= 0; }

		public static implicit operator BigDecimal(int iValue) { return new BigDecimal((long)iValue); }
		public static implicit operator BigDecimal(long lValue) { return new BigDecimal(lValue); }
		public static implicit operator BigDecimal(float fValue) { return new BigDecimal(fValue); }
		public static implicit operator BigDecimal(double dValue) { return new BigDecimal(dValue); }
		public static implicit operator BigDecimal(decimal mValue) { return new BigDecimal(mValue); }

		// Whole-number conversions cut the fraction toward zero and throw when out of range.
		public static explicit operator int(BigDecimal v) { return (int)v.Truncate(); }
		public static explicit operator long(BigDecimal v) { return (long)v.Truncate(); }
		public static explicit operator float(BigDecimal v) { return float.Parse(v.ToString(), CultureInfo.InvariantCulture); }
		public static explicit operator double(BigDecimal v) { return double.Parse(v.ToString(), CultureInfo.InvariantCulture); }
		public static explicit operator decimal(BigDecimal v) { return decimal.Parse(v.ToString(), CultureInfo.InvariantCulture); }

		BigInteger Truncate()
		{
			return m_iUnscaled / BigInteger.Pow(10, m_iScale);
		}

		public int CompareTo(BigDecimal other)
		{
			Align(this, other, out BigInteger ia, out BigInteger ib, out int iScale);
			return ia.CompareTo(ib);
		}

		public int CompareTo(object obj)
		{
			return obj == null ? 1 : CompareTo((BigDecimal)obj);
		}

		// Values are kept normalized, so equal values have equal fields.
		public bool Equals(BigDecimal other)
		{
			return m_iScale == other.m_iScale && m_iUnscaled == other.m_iUnscaled;
		}

		public override bool Equals(object obj)
		{
			return obj is BigDecimal && Equals((BigDecimal)obj);
		}

		public override int GetHashCode()
		{
			return m_iUnscaled.GetHashCode() ^ m_iScale;
		}

		public override string ToString()
		{
			string strDigits = BigInteger.Abs(m_iUnscaled).ToString(CultureInfo.InvariantCulture);
			if (m_iScale > 0)
			{
				strDigits = strDigits.PadLeft(m_iScale + 1, '0');
				strDigits = strDigits.Insert(strDigits.Length - m_iScale, ".");
			}
			return m_iUnscaled.Sign < 0 ? "-" + strDigits : strDigits;
		}
	}
}
