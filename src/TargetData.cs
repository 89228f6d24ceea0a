/*
 * Holds an item together with a Binding flag and has no behaviour of its own.
 */
using UnityEngine;

public class TargetData 
{
	public TargetData()
	{
	}

	public InterMsg.InterItem it;
	public bool Binding;
}
