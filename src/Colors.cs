/// <summary>
/// Provides the collection of a standard CSS colors.
/// </summary>
public enum Colors
{
    /// <summary>
    /// The name of the aqua color, #00FFFF hex-value.
    /// </summary>
    aqua,

    /// <summary>
    /// The name of the black color, #000000 hex-value.
    /// </summary>
    black,

    /// <summary>
    /// The name of the blue color, #0000FF hex-value.        
    /// </summary>
    blue,

    /// <summary>
    /// The name of the brown color, #A52A2A hex-value.
    /// </summary>
    brown,

    /// <summary>
    /// The name of the cyan color, #00FFFF hex-value.
    /// </summary>
    cyan,

    /// <summary>
    /// The name of the dark blue color, #0000A0 hex-value.   
    /// </summary>
    darkblue,
    
    /// <summary>
    /// The name of the fuchsia color, #FF00FF hex-value.
    /// </summary>
    fuchsia,
    
    /// <summary>
    /// The name of the green color, #008000 hex-value.
    /// </summary>
    green,

    /// <summary>
    /// The name of the grey color, #808080 hex-value.
    /// </summary>
    grey,

    /// <summary>
    /// The name of the light blue color, #ADD8E6 hex-value.  
    /// </summary>
    lightblue,

    /// <summary>
    /// The name of the lime color, #00FF00 hex-value.
    /// </summary>
    lime,

    /// <summary>
    /// The name of the magenta color, #FF00FF hex-value.
    /// </summary>
    magenta,

    /// <summary>
    /// The name of the maroon color, #800000 hex-value.
    /// </summary>
    maroon,

    /// <summary>
    /// The name of the navy color, #000080 hex-value.       
    /// </summary>
    navy,

    /// <summary>
    /// The name of the olive color, #808000 hex-value.
    /// </summary>
    olive,

    /// <summary>
    /// The name of the purple color, #800080 hex-value.      
    /// </summary>
    purple,

    /// <summary>
    /// The name of the red color, #FF0000 hex-value.
    /// </summary>
    red,

    /// <summary>
    /// The name of the silver color, #C0C0C0 hex-value.   
    /// </summary>
    silver,

    /// <summary>
    /// The name of the teal color, #008080 hex-value.
    /// </summary>
    teal,

    /// <summary>
    /// The name of the white color, #FFFFFF hex-value.       
    /// </summary>
    white,

    /// <summary>
    /// The name of the yellow color, #FFFF00 hex-value.   
    /// </summary>
    yellow 
}
