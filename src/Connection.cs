/*
 * An empty component with no fields or methods; it adds no behaviour to its object.
 */
using UnityEngine;

public class Connection : MonoBehaviour
{

   


}
