// Replacement for Easy Save (ES3): keyed values in one JSON file under Application.persistentDataPath, AES-encrypted.
// File (settings.path, default "SaveFile.es3"): with EncryptionType.AES it is salt(16) + IV(16) + AES-256-CBC of the
// UTF-8 JSON object {key: value, ...}; the key is PBKDF2-SHA256(password, salt); salt and IV are new on every write.
// With EncryptionType.None the file is the plain JSON object.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Settings
{
    public ES3.EncryptionType encryptionType;
    public string encryptionPassword;
    public string path = "SaveFile.es3";

    public ES3Settings(ES3.EncryptionType encryptionType, string encryptionPassword)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = encryptionPassword;
    }

    internal string FullPath => Path.Combine(Application.persistentDataPath, path);
}

public static class ES3
{
    public enum EncryptionType { None, AES }

    private const int SaltSize = 16, Iterations = 10000;
    private static readonly object Gate = new object();

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        lock (Gate)
        {
            var data = Read(settings);
            data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            Write(settings, data);
        }
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
    {
        lock (Gate)
        {
            var data = Read(settings);
            return data.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
        }
    }

    private static JObject Read(ES3Settings settings)
    {
        var file = settings.FullPath;
        if (!File.Exists(file)) return new JObject();
        var bytes = File.ReadAllBytes(file);
        if (settings.encryptionType == EncryptionType.AES)
        {
            using var aes = CreateAes(settings.encryptionPassword, bytes.AsSpan(0, SaltSize).ToArray());
            bytes = aes.DecryptCbc(bytes.AsSpan(SaltSize + 16), bytes.AsSpan(SaltSize, 16));
        }
        return JObject.Parse(Encoding.UTF8.GetString(bytes));
    }

    private static void Write(ES3Settings settings, JObject data)
    {
        var bytes = Encoding.UTF8.GetBytes(data.ToString(Formatting.None));
        if (settings.encryptionType == EncryptionType.AES)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            using var aes = CreateAes(settings.encryptionPassword, salt);
            var iv = RandomNumberGenerator.GetBytes(16);
            var cipher = aes.EncryptCbc(bytes, iv);
            bytes = new byte[SaltSize + 16 + cipher.Length];
            salt.CopyTo(bytes, 0);
            iv.CopyTo(bytes, SaltSize);
            cipher.CopyTo(bytes, SaltSize + 16);
        }
        var file = settings.FullPath;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file + ".tmp", bytes);
        File.Move(file + ".tmp", file, true);
    }

    private static Aes CreateAes(string password, byte[] salt)
    {
        var aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, Iterations, HashAlgorithmName.SHA256, 32);
        return aes;
    }
}
