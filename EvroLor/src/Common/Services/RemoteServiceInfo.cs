/*
 * Describes a remote service by name and path, and takes the host name from the path.
 */
using System;

namespace Evrolor.Common.Services
{
    public class RemoteServiceInfo
    {
        public string ServiceName { get; set; }
        public string ServicePath { get; set; }

        public string MachineName
        {
            get
            {
                string machineName = null;
                Uri uri = new Uri(ServicePath);
                // Only a UNC path such as \\server\share\svc yields a host, here "server". Other
                // paths give null. A null or relative ServicePath makes the Uri constructor throw.
                if (uri.IsUnc)
                {
                    machineName = uri.DnsSafeHost;
                }

                return machineName;
            }
        }
    }
}
