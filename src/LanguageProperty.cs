/*
 * Empty marker PropertyAttribute, carrying no data, for tagging serialized fields.
 */
using UnityEngine;
 
public class LanguageProperty : PropertyAttribute
{
}
