/*
 * Defines a two-value enum that tells image targets from text targets, with Image as zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElriNex.Palettes
{
public enum Type
{
    Image,
    Text
}

}
