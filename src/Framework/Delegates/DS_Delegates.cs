namespace Framework.Delegates
{
    #region Void Delegates
    /// <summary>
    /// Delegate that has no input arguments nor output
    /// </summary>
    public delegate void SimpleDelegate();
    /// <summary>
    /// Delegate that has one input argument of type T
    /// </summary>
    public delegate void SimpleDelegate<T>(T item);
    /// <summary>
    /// Delegate that has two input arguments of type T and U
    /// </summary>
    public delegate void SimpleDelegate<T, U>(T itemT, U itemU);
    #endregion
}
