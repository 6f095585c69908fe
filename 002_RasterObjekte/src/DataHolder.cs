    /// <summary>
    /// Serializable x, y, z triple used in inspector lists such as colorData.
    /// </summary>
    [System.Serializable]
    public class DataHolder<X, Y, Z>
    {
        public X x;
        public Y y;
        public Z z;
    }
