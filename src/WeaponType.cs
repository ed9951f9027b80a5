/*
 * Lists the weapon kinds; their values follow declaration order, starting at zero.
 */
using UnityEngine;

public enum WeaponType {

    Normail,
    Maokly,
    Lazer,
    Khraba,
    Shootgun,
    seaf,
    reflected

}
