namespace Framework.Data
{
    /// <summary>
    /// All the variable types available
    /// </summary>
    public enum EVariableType { 
        /// <summary>
        /// Kinds of values a variable can hold; the order sets the serialized values.
        /// </summary>
        BoolType, 
        IntType, 
        FloatType, 
        StringType,
        ObjectType
    }
}
