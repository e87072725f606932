/*
 * Declares two native ODBC driver manager calls. SQLAllocEnv fills an environment handle, which
 * SQLDataSources then takes to list data source names and driver descriptions into caller-sized
 * StringBuilder buffers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CimToolsUtilities.SQLLoader
{
    public static class OdbcWrapper
    {
        [DllImport("odbc32.dll")]
        public static extern Int32 SQLDataSources(Int32 EnvHandle, Int32 Direction,
           StringBuilder ServerName, Int32 ServerNameBufferLenIn, ref Int32 ServerNameBufferLenOut,
           StringBuilder Driver, Int32 DriverBufferLenIn, ref Int32 DriverBufferLenOut);

        [DllImport("odbc32.dll")]
        public static extern Int32 SQLAllocEnv(ref Int32 EnvHandle);
    }
}
