/*
 * Empty base parameter type; the subclass only adds a settable RouletteId string.
 */
using UnityEngine;
public class FUEParams {
    public FUEParams() {
			
		}
}

public class RouletteFUEParams: FUEParams {

	public RouletteFUEParams() {
			
	}

	public string RouletteId {
		get;
		set;
    }
}
