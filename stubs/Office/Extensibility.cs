// Stand-in for the add-in designer interface (Extensibility.IDTExtensibility2) through which Excel
// connects a COM automation add-in. It is not the real API: only what this project calls.
using System;

namespace Extensibility
{
	public enum ext_ConnectMode { ext_cm_AfterStartup, ext_cm_Startup }

	public enum ext_DisconnectMode { ext_dm_HostShutdown, ext_dm_UserClosed }

	public interface IDTExtensibility2
	{
		void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);

		void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);

		void OnAddInsUpdate(ref Array custom);

		void OnStartupComplete(ref Array custom);

		void OnBeginShutdown(ref Array custom);
	}
}
