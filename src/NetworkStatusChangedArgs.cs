/*
 * Event data that carries a single flag saying whether the network is available.
 */
namespace CheckFWHash
{
    public class NetworkStatusChangedArgs : System.EventArgs
    {
        bool isAvailable;

        public NetworkStatusChangedArgs(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }

        public bool IsAvailable
        {
            get { return isAvailable; }
        }
    }
}
