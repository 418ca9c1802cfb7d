// Stand-in for the ServerEvents namespace: only the namespace is used (PaymentHelper's using).
namespace ServerEvents
{
    internal static class NamespaceMarker
    {
    }
}
