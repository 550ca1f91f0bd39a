/// <summary>
/// Sets the types of the buttons.
/// </summary>
public enum ButtonTypes
{
    /// <summary>
    /// Not defined.
    /// </summary>
    NotDefined,

    /// <summary>
    /// Previous button.
    /// </summary>
    Previous,

    /// <summary>
    /// Next button.
    /// </summary>
    Next
}
