namespace BradaTo.ViewModel
{
    /// <summary>
    /// How a device's address is given: an IP address or a DNS name.
    /// </summary>
    public enum ConnectionTypes
    {
        ADDRESS_IP,
        ADDRESS_DNS
    }
}
