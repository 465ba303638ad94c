/*
 * Plain data pair of an int id and a 64-bit value, with no behavior.
 */
using UnityEngine;

public class achieve  {
    public int id;
    public long val;
}
