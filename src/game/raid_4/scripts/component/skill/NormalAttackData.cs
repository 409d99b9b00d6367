// The normal attack's motion data on a unit prefab (read by AttackComponent).
public class NormalAttackData : AttackData
{
}
