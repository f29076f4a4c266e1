/*
 * Empty Unity PropertyAttribute with no data, used as a field marker.
 */
using UnityEngine;
 
public class LanguageKeyProperty : PropertyAttribute
{
}
