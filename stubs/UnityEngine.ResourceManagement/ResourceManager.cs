// Stand-in for UnityEngine.ResourceManagement.ResourceManager: makes finished operations around a ready result.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement
{
    public class ResourceManager
    {
        public AsyncOperationHandle<TObject> CreateCompletedOperation<TObject>(TObject result, string errorMsg)
        {
            bool failed = !string.IsNullOrEmpty(errorMsg);
            return new AsyncOperationHandle<TObject>(result, failed ? AsyncOperationStatus.Failed : AsyncOperationStatus.Succeeded, failed ? new Exception(errorMsg) : null);
        }
    }
}
