/*
 * Monster AI with no behaviour of its own beyond MonsterAIComponent.
 */
using UnityEngine;

public class MonsterAIEmptyTargetComponent : MonsterAIComponent {

    public MonsterAIEmptyTargetComponent(ComponentController _con) : base(_con)
	{
	}
}
