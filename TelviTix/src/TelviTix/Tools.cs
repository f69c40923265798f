using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using DataAccess;

namespace TelviTix
{
    public static partial class ObjectTools
    {
        /// <summary>
        /// Tools.ConvertValue called on the value.
        /// </summary>
        public static T ConvertValue<T>(this object value) => Tools.ConvertValue<T>(value);

        public static T2? ConvertValue<T1, T2>(this object value, IDictionary<T1, T2> map) where T2 : struct => Tools.ConvertValue(value, map);
    }

    public static class Tools
    {
        #region Conversion

        /// <summary>
        /// A null or DBNull value gives default(T); any other value goes through DataTools.ForceCast.
        /// </summary>
        public static T ConvertValue<T>(object value) =>
            value == null || value == DBNull.Value ? default : DataTools.ForceCast<T>(value);

        /// <summary>
        /// Maps a coded column through the dictionary; a null or DBNull value gives null.
        /// </summary>
        public static T2? ConvertValue<T1, T2>(object value, IDictionary<T1, T2> map) where T2 : struct =>
            value == null || value == DBNull.Value ? null : map[ConvertValue<T1>(value)];

        /// <summary>
        /// Maps a coded column through the dictionary for non-nullable fields; a null or DBNull value
        /// gives default(T2).
        /// </summary>
        public static T2 ConvertValue2<T1, T2>(this object value, IDictionary<T1, T2> map) =>
            value == null || value == DBNull.Value ? default : map[ConvertValue<T1>(value)];

        /// <summary>
        /// Lazy projection of every item, like Select.
        /// </summary>
        public static IEnumerable<TResult> Convert<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            foreach (var item in source)
                yield return selector(item);
        }

        public static IEnumerable<T> GetObjectList<T>(IEnumerable<IEnumerable<KeyValuePair<string, object>>> dataList) => dataList.GetObjectList<T>();

        #endregion

        #region Collections

        /// <summary>
        /// Returns a new array with the item appended; the source array is left unchanged. A null
        /// array counts as empty.
        /// </summary>
        public static T[] Add<T>(this T[] array, T item)
        {
            array = array ?? Array.Empty<T>();
            var result = new T[array.Length + 1];
            array.CopyTo(result, 0);
            result[array.Length] = item;
            return result;
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (!dictionary.TryGetValue(key, out TValue value))
                dictionary.Add(key, value = valueFactory(key));
            return value;
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.TryGetValue(key, out TValue existing))
                return existing;
            dictionary.Add(key, value);
            return value;
        }

        /// <summary>
        /// Returns false when the key already holds an equal value, so nothing changed.
        /// </summary>
        public static bool SetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.TryGetValue(key, out TValue existing) && EqualityComparer<TValue>.Default.Equals(existing, value))
                return false;
            dictionary[key] = value;
            return true;
        }

        #endregion

        #region Type checks

        public static bool IsNumeric(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort) ||
                type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong) || IsReal(type);
        }

        public static bool IsReal(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }

        /// <summary>
        /// A date with no time part.
        /// </summary>
        public static bool IsDate(object value) => value is DateTime d && d.TimeOfDay == TimeSpan.Zero;

        /// <summary>
        /// A TimeSpan, or a DateTime that holds only a time of day.
        /// </summary>
        public static bool IsTime(object value) => value is TimeSpan || value is DateTime d && d.Date == DateTime.MinValue.Date && d.TimeOfDay != TimeSpan.Zero;

        public static bool IsDateTime(object value) => value is DateTime;

        public static bool IsValidEMail(this string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                var address = new MailAddress(email);
                return address.Address == email.Trim() && address.Host.Contains('.');
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        #region Dates

        /// <summary>
        /// The date part of date with time as its time of day.
        /// </summary>
        public static DateTime SetTime(DateTime date, TimeSpan time) => date.Date + time;

        #endregion

        #region Streams and files

        public static void Save(this Stream stream, string file)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            using (var fileStream = File.Create(file))
                stream.CopyTo(fileStream);
        }

        public static string ReadAllText(this Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
                return reader.ReadToEnd();
        }

        public static byte[] ToArray(this Stream stream)
        {
            if (stream is MemoryStream memoryStream)
                return memoryStream.ToArray();
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        public static bool HasWriteAccessToFolder(string folder)
        {
            try
            {
                var file = Path.Combine(folder, Path.GetRandomFileName());
                using (File.Create(file, 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Encoding and encryption

        public static string ToBase64String(byte[] data) => System.Convert.ToBase64String(data);

        /// <summary>
        /// Lower-case hexadecimal MD5 of the data.
        /// </summary>
        public static string ToMD5Hash(this byte[] data) => System.Convert.ToHexStringLower(MD5.HashData(data));

        /// <summary>
        /// AES with a key derived from the password; a random IV leads the hexadecimal result, so
        /// the same text encrypts differently every time. A null text stays null.
        /// </summary>
        public static string EncryptHex(string text, string password)
        {
            if (text == null)
                return null;
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty));
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                return System.Convert.ToHexString(aes.IV) + System.Convert.ToHexString(cipher);
            }
        }

        public static string DecryptHex(string hex, string password)
        {
            if (hex == null)
                return null;
            var data = System.Convert.FromHexString(hex);
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty));
                var iv = data.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), iv));
            }
        }

        /// <summary>
        /// The prefix followed by 16 random hexadecimal digits.
        /// </summary>
        public static string GetUniqueKey(string prefix) => prefix + System.Convert.ToHexString(RandomNumberGenerator.GetBytes(8));

        #endregion
    }
}
