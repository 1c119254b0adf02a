using UnityEngine;

internal class ElementSequence
{
    public ElementSequence()
    {
       
    }
}
