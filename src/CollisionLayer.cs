/// <summary>
/// Unity layer numbers of the combat arena's colliders. Trash is 31, the layer CombatManager tests
/// its trash against; TrashBag and TrashEnemy take the two free layers below it.
/// </summary>
public enum CollisionLayer
{
    TrashBag = 29,
    TrashEnemy = 30,
    Trash = 31
}
