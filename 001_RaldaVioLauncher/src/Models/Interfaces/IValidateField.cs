namespace RaldaVio.Launcher.Models.Interfaces
{
	/// <summary>
	/// Validate() checks for empty or null, while Validate(bool) only sets the state.
	/// </summary>
	public interface IValidateField
	{
		/// <summary>
		/// Validate is Empty or Null and Change the status.
		/// </summary>
		/// <returns>Return Validate State.</returns>
		bool Validate();

		/// <summary>
		/// Validate Node Field.
		/// </summary>
		bool ValidateRelatedField();

		/// <summary>
		/// Change state validate.
		/// </summary>
		/// <param name="validateState"></param>
		void Validate(bool validateState);
	}
}
