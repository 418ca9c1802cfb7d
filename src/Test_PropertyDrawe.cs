/*
 * Holds sample data for the inspector: an int limited to 1–10 and serializable Ingredient values,
 * one single and one array. Update does nothing.
 */
using System;
using UnityEngine;

public class Test_PropertyDrawe : MonoBehaviour
{
    [Range(1, 10)] public int myInt;

    [Serializable]
    public class Ingredient {
        public string name;
        public int amount = 1;
        public IngredientUnit unit;
    }

    public enum IngredientUnit {Spoon, Cup, Bowl, Piece}
    public Ingredient potionResult;
    public Ingredient[] potionIngredients;

    void Update ()
    {
	
	}
}
