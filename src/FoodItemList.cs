/*
 * Creates one FoodItem row per entry of StaticGameData.FoodInfoList, in list order, and calls
 * SetData on each before its Start runs.
 */
using UnityEngine;

public class FoodItemList : MonoBehaviour
{
    public FoodItem FoodItemPrefab;

    private void Start()
    {
        foreach (var foodInfo in StaticGameData.FoodInfoList)
        {
            var foodItem = Instantiate(FoodItemPrefab);
            foodItem.transform.SetParent(transform, false);
            foodItem.SetData(foodInfo);
        }
    }
}
