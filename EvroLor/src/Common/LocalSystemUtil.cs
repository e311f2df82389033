using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;

namespace Evrolor.Common
{
  public class LocalSystemUtil
  {
    /// <summary>
    /// Die Informationen werden als einen String zurückgegeben der Form :
    /// "<ProductName> v.x.y.z"
    /// </summary>
    /// <returns>"<ProductName> v.x.y.z"</returns>
    public static string ApplicationInfoDescription(Type typ)
    {
      var appName = typ.Assembly.GetName();
      return $"{appName.Name} v{appName.Version.ToString()}";
    }

    ///<summary>
    /// Gibt die erste IPv4-Adresse des Rechners als Zahl zurück, 0 wenn er keine hat
    /// </summary>
    public static long IPData()
    {
      return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork)?.Address ?? 0;
    }
  }
}
