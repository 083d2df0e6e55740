namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// A remembered FTP login. Two credentials are equal when server, user name and password are.
    /// </summary>
    public class FTPCredential
    {
        public string Uri { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as FTPCredential;
            return other != null && other.Uri == this.Uri && other.UserName == this.UserName && other.Password == this.Password;
        }

        public override int GetHashCode()
        {
            return (this.Uri ?? string.Empty).GetHashCode() ^ (this.UserName ?? string.Empty).GetHashCode();
        }
    }
}
