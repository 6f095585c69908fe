// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T>: an already finished operation with its result; yielding it in a coroutine continues at once.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        private readonly bool valid;
        private readonly TObject result;
        private readonly AsyncOperationStatus status;
        /// <summary>
        /// The exception is stored but never exposed; Unity's handle gives it through
        /// OperationException.
        /// </summary>
        private readonly Exception exception;

        internal AsyncOperationHandle(TObject result, AsyncOperationStatus status, Exception exception)
        {
            valid = true;
            this.result = result;
            this.status = status;
            this.exception = exception;
        }

        public bool IsValid() { return valid; }
        public bool IsDone { get { return valid; } }
        public TObject Result { get { return result; } }
        public AsyncOperationStatus Status { get { return status; } }
        public Task<TObject> Task { get { return System.Threading.Tasks.Task.FromResult(result); } }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !IsDone; }
        void IEnumerator.Reset() { }
    }
}
