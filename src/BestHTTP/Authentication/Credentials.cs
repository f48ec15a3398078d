using System;
using BestHTTP;
using BestHTTP.Authentication;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Representation of an Authentication Credentials.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// Type of the Authentication.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// Well, the User Name;)
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Constructor that sets the Type falue to Unknown.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }
        
        /// <summary>
        /// Full constructor.
        /// </summary>
        /// <param name="type">Type of the Authentication</param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
		public Credentials(AuthenticationTypes type, string userName, string password)
        {
            // All three values are set only here and are read-only afterwards, so a credential
            // cannot change once built.
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }    
}
