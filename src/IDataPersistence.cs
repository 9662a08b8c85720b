/*
 * Lets an object read its state from, and write it into, a GameData passed by reference.
 */
using UnityEngine;

public interface IDataPersistence
{


    void LoadData(ref GameData data);



    void SaveData(ref GameData data);

}
