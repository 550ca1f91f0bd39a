// Stand-in for the asset store's star effect (starFxController): state only, the stars shown are kept in ea.
using UnityEngine;

public class starFxController : MonoBehaviour
{
    public int ea;
}
