namespace WikiLinks.Models
{
    /// <summary>
    /// The kinds of item that the YAML's "type" key carries.
    /// </summary>
    public enum MemberType
    {
        Namespace,
        Class,
        Interface,
        Struct,
        Enum,
        Delegate,
        Field,
        Property,
        Event,
        Constructor,
        Method,
        Operator,
    }
}
