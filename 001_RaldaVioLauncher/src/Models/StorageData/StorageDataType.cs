/*
 * Uses the same numbers as RegistryValueKind, from NONE at -1 to Q_WORD at 11.
 */
namespace RaldaVio.Launcher.Models.StorageData
{
	public enum StorageDataType
	{
		NONE = -1,
		UNKNOWN,
		STRING,
		EXPAND_STRING,
		BINARY,
		D_WORD,
		MULTI_STRING = 7,
		Q_WORD = 11
	}
}
