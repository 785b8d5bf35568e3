namespace TeltaZo
{
    public partial class DaltaraGlobal
    {
        /// <summary>
        /// The address of the relay service web requests go through; null (as here) sends them
        /// straight to the public endpoint. Subclasses override to supply one.
        /// </summary>
        public virtual string CUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The client of the relay service.
        /// </summary>
        public readonly SrpcClient SrpcC = new SrpcClient();
    }
}
