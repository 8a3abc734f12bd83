/*
 * Weapon tost type; it declares no members beyond ITost's.
 */
using System;

[Serializable]
public class WeaponTost : ITost
{
}
