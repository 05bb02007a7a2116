/*
 * Holds cache connection settings and turns them into a comma-separated client connection string.
 * Equality and hashing use only the connection fields, so configs differing only in
 * MemoryCacheMode, FallbackToMemory, IsEnable or Prefix count as equal.
 */
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Connector.RedisLite;

[System.Serializable]
public class RedisConfig
{
    public string Host { get; set; } = "";
    public bool MemoryCacheMode { get; set; } = false;
    public bool FallbackToMemory { get; set; }
    public int Port { get; set; } = 0;
    public int DbNum { get; set; } = 0;
    public string Password { get; set; } = "";
    public bool AbortConnect { get; set; } = false;
    public bool SSL { get; set; } = false;
    public bool IsEnable { get; set; } = false;
    public string Prefix { get; set; } = "";
    public string ConnectionString
    {
        get
        {
            var opts = new List<string>();
            // Host and port always come first; default Port 0 yields "host:0".
            opts.Add(Host + ":" + Port);
            if (!string.IsNullOrEmpty(Password))
                opts.Add("password=" + Password);
            // bool.ToString gives "True", so it is lowercased to "ssl=true".
            opts.Add("ssl=" + SSL.ToString().ToLowerInvariant());
            opts.Add("abortconnect=" + AbortConnect.ToString().ToLowerInvariant());
            // For example, "cache:6380,password=pw,ssl=true,abortconnect=false". DbNum is never
            // part of the string.
            return string.Join(",", opts.ToArray());
        }
    }

    public override bool Equals(object obj)
    {
        var other = obj as RedisConfig;
        return other is not null &&
               string.Equals(Host, other.Host) &&
               Port == other.Port &&
               DbNum == other.DbNum &&
               string.Equals(Password, other.Password) &&
               SSL == other.SSL &&
               AbortConnect == other.AbortConnect;
    }

    /// <summary>
    /// Hashes the same fields Equals compares, so equal configs hash alike.
    /// </summary>
    public override int GetHashCode() =>
        System.HashCode.Combine(Host, Port, DbNum, Password, SSL, AbortConnect);
}
