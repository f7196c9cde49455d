/*
 * Class with only an empty default constructor; it holds no state.
 */
using UnityEngine;

public class FacebookBrasil
{
    public FacebookBrasil()
    {
    }
}
