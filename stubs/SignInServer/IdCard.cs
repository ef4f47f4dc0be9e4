// Plain stand-in for the sign-in server's real-name check: reads the birth date of an 18-digit PRC resident ID number.
using System;
using System.Globalization;

namespace SignInServer
{
    public static class IdCard
    {
        static readonly int[] Weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };

        /// <summary>True for a well-formed ID (17 digits + digit/X, real birth date not after today, ISO 7064 MOD 11-2 check digit).</summary>
        public static bool TryBirthDate(string id, DateTime today, out DateTime birth)
        {
            birth = default;
            if (id == null || id.Length != 18)
                return false;
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                if (id[i] < '0' || id[i] > '9')
                    return false;
                sum += (id[i] - '0') * Weights[i];
            }
            if (char.ToUpperInvariant(id[17]) != "10X98765432"[sum % 11])
                return false;
            return DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth)
                && birth.Year >= 1900 && birth <= today.Date;
        }

        /// <summary>2 for an adult (18 or older on the given day), 1 for a minor.</summary>
        public static int AccountType(DateTime birth, DateTime today)
        {
            return birth.AddYears(18) <= today.Date ? 2 : 1;
        }
    }
}
