// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus: how an Addressables operation ended.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }
}
