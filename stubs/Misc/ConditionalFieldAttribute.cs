// Stand-in for the ConditionalField inspector attribute (MyBox): a marker; the inspector is not drawn here.
using UnityEngine;

public class ConditionalFieldAttribute : PropertyAttribute
{
    public ConditionalFieldAttribute(string fieldToCheck)
    {
    }
}
