/*
 * Stages of running the client, with NONE as the zero default.
 */
using System;

namespace RaldaVio.Launcher.Models.ClientControls.Run
{
	[Serializable]
	public enum RunProcessType
	{
		NONE,
		UPDATE_USER_INFO,
		WAIT_PATCH,
		IS_RUNNIG,
		CLOSE,
		WAIT_RUN
	}
}
