// The sign-in of an account: its id, login name and password (Account.temp_data, DOWConflict.login).
public class LoginData
{
	public int user_id;
	public string login_name;
	public string password;

	/// <summary>
	/// Stores the values as given, without any checks.
	/// </summary>
	public LoginData(int user_id, string login_name, string password)
	{
		this.user_id = user_id;
		this.login_name = login_name;
		this.password = password;
	}
}
