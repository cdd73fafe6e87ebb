/*
 * Instantiates one line object for each costume piece of the chosen type and lays them out in a
 * grid. Only pieces whose position in the list falls between startPercent and endPercent are
 * placed. Columns fill by increasing y in steps of yDistanceOffset, then move right by
 * xDistanceOffset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CostumeFactorySceneBuilder : MonoBehaviour
{
    public GameObject CharacterLineObj;
    private int counterX;
    private int counterY;
    public CostumeType ofType;
    public float startPercent;
    public float yDistanceOffset = 2f;

    public float xDistanceOffset = 12f;
    public float endPercent = 1f;
    private void Start()
    {
        this.counterX = 0;
        this.counterY = 0;
        List<CostumePieceInfo> list = GameVarDatabase.AllCostumeInfos().Where(o => o.Type == this.ofType).ToList();
        // Column height is the ceiling of the square root of the full piece count; for example, 10
        // pieces give columns of 4.
        int columnHeight = Mathf.CeilToInt(Mathf.Sqrt(list.Count));
        for (int index = 0; index < list.Count; ++index)
        {
            // Both bounds are inclusive. With 10 pieces, startPercent 0.5 and endPercent 1 place
            // indexes 5 to 9.
            if ((double)index / list.Count >= this.startPercent && (double)index / list.Count <= this.endPercent)
            {
                GameObject line = UnityEngine.Object.Instantiate(this.CharacterLineObj) as GameObject;
                line.GetComponent<CostumeInfoSource>().PieceInfo = list[index];
                line.transform.localPosition = new Vector3(this.counterX * this.xDistanceOffset, this.counterY * this.yDistanceOffset, 0.0f);
                ++this.counterY;
                if (this.counterY == columnHeight)
                {
                    this.counterY = 0;
                    ++this.counterX;
                }
            }
        }
    }
}
