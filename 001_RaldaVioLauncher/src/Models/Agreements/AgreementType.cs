/*
 * Kinds of agreement, with NONE as the zero default.
 */
namespace RaldaVio.Launcher.Models.Agreements
{
	public enum AgreementType
	{
		NONE,
		LICENSE,
		GDPR,
		PP_Agreement,
		OCULUS
	}
}
