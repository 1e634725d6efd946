// Stand-in for the USecurity MD5 helper: lowercase hex of MD5 over UTF-8.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    public static class Md5
    {
        public static string ComputeHash(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
