/*
 * Stores a four-part version number, reads it from and writes it as dot-separated text, and
 * compares versions part by part. The string constructor and the explicit cast both parse through
 * FromString. Every comparison operator calls the private Compare method and returns false when
 * either side is null.
 */
using System;

namespace RaldaVio.Launcher.Update.Model
{
    [Serializable]
    public class VersionObject
    {
        public const string CHAR_SEPARATOR = ".";
        public int Major;
        public int Minor;
        public int Patch;
        public int Revision;

        public VersionObject()
        {
            Major = 0;
            Minor = 0;
            Patch = 0;
            Revision = 0;
        }
        /// <summary>
        /// Any part that is not passed stays at the int default of zero. Each longer constructor
        /// chains to the next shorter one and sets one more part.
        /// </summary>
        public VersionObject(int major)
        {
            Major = major;
        }
        public VersionObject(int major, int minor) : this(major)
        {
            Minor = minor;
        }
        public VersionObject(int major, int minor, int patch) : this(major, minor)
        {
            Patch = patch;
        }
        public VersionObject(int major, int minor, int patch, int revision) : this(major, minor, patch)
        {
            Revision = revision;
        }
        public VersionObject(string version)
        {
            FromString(version);
        }

        #region Methods
        /// <summary>
        /// This returns false only when parsing throws. Empty input resets every part to zero.
        /// Input with a single part, such as "5", leaves the fields unchanged and still returns
        /// true.
        /// </summary>
        public bool FromString(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                Major = 0; Minor = 0; Patch = 0; Revision = 0;
                return true;
            }
            try
            {
                // For example, "2.1.7" gives Major 2, Minor 1 and Patch 7, and Revision becomes 0
                // because there is no fourth part. Any parts after the fourth are ignored.
                string[] s = version.Split(CHAR_SEPARATOR.ToCharArray());
                if (s.Length >= 2)
                {
                    Major = App.TryParseString(s[0]);
                    Minor = App.TryParseString(s[1]);
                    Patch = s.Length > 2 ? App.TryParseString(s[2]) : 0;
                    Revision = s.Length > 3 ? App.TryParseString(s[3]) : 0;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Can`t parce version from [" + version + "]");
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return $"{Major}{CHAR_SEPARATOR}{Minor}{CHAR_SEPARATOR}{Patch}{CHAR_SEPARATOR}{Revision}";
        }
        // For comparing versions
        public int ToInt()
        {
            if (string.IsNullOrEmpty(ToString()))
            {
                return -1;
            }
            try
            {
                return App.TryParseString(ToString().Replace(CHAR_SEPARATOR, ""));
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private static int Compare(VersionObject a, VersionObject b)
        {
            if (a.Major != b.Major) return a.Major.CompareTo(b.Major);
            if (a.Minor != b.Minor) return a.Minor.CompareTo(b.Minor);
            if (a.Patch != b.Patch) return a.Patch.CompareTo(b.Patch);
            return a.Revision.CompareTo(b.Revision);
        }

        public static bool operator >(VersionObject a, VersionObject b)
        {
            // This class does not overload ==, so this is a reference check. When either side is
            // null, a < b and a >= b are both false.
            if (a == null)
            {
                return false;
            }

            if (b == null)
            {
                return false;
            }


            return Compare(a, b) > 0;
        }

        public static bool operator >=(VersionObject a, VersionObject b)
        {
            if (a == null)
            {
                return false;
            }

            if (b == null)
            {
                return false;
            }
            return Compare(a, b) >= 0;
        }

        public static bool operator <(VersionObject a, VersionObject b)
        {
            if (a == null)
            {
                return false;
            }

            if (b == null)
            {
                return false;
            }
            return Compare(a, b) < 0;
        }

        public static bool operator <=(VersionObject a, VersionObject b)
        {
            if (a == null)
            {
                return false;
            }

            if (b == null)
            {
                return false;
            }
            return Compare(a, b) <= 0;
        }
        public static explicit operator VersionObject(string version)
        {
            return new VersionObject(version);
        }

        #endregion
    }

}
