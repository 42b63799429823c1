// Stand-in for Unity Purchasing's receipt validation namespace (UnityEngine.Purchasing.Security): the game imports it but calls nothing in it; this declaration makes the namespace exist.
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
    }
}
