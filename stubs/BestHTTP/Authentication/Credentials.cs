// Stand-in for BestHTTP's Authentication.Credentials: a user name and a password.
namespace BestHTTP.Authentication
{
    public class Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }

        public Credentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
