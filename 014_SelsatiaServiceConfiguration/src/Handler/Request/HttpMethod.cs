namespace Selsatia.Service.Configuration.Handler.Request
{
    /// <summary>
    /// The HTTP method of a request, compared by its upper case name.
    /// </summary>
    public class HttpMethod
    {
        public static readonly HttpMethod Get = new HttpMethod("GET");
        public static readonly HttpMethod Post = new HttpMethod("POST");
        public static readonly HttpMethod Put = new HttpMethod("PUT");
        public static readonly HttpMethod Delete = new HttpMethod("DELETE");

        public HttpMethod(string value)
        {
            this.Value = value.ToUpperInvariant();
        }

        public string Value { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is HttpMethod other && other.Value == this.Value;
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
