using System;
using System.Collections.Generic;

namespace Hydra.HydraCommon.Utils
{
    public static class StringUtils
    {
        //
        // returns the input string path with \ replaced to /
        // to be compatible with unix paths
        //
        public static string ToUnixPath(string path)
        {
            return path.Replace("\\", "/");
        }

        public static string RemoveSubstring(string source, string remove)
        {
            int index = source.IndexOf(remove);
            string cleaned = (index < 0) ? source : source.Remove(index, remove.Length);
            return cleaned.Length == source.Length ? cleaned : RemoveSubstring(cleaned, remove);
        }
    }
}
