/*
 * A Bullet subclass with no members of its own.
 */
using UnityEngine;

public class BulletSpark : Bullet {

}
