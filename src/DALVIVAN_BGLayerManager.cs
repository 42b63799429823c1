/*
 * Scrolls a row of layer pieces left at a fixed speed and recycles them so the layer repeats
 * without end. Start records the first piece's position and width and picks the depth. Update then
 * moves every piece. Once the tracked piece passes x = -5, it moves the piece behind that one to
 * the right end of the row and advances the tracked index cyclically.
 */
using UnityEngine;

public class DALVIVAN_BGLayerManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] layerPieces;
    [SerializeField]
    float speed;
    [SerializeField]
    bool isForeGround;
    int currentPiece;
    Vector3 keyPosition;
    float pieceWidth;
    float currentZ;

    void Start()
    {
        if (layerPieces.Length > 0)
        {
            keyPosition = layerPieces[0].transform.position;
            // Only the first piece is measured, and this width is used as the spacing for every
            // recycled piece.
            pieceWidth = layerPieces[0].transform.GetComponent<Renderer>().bounds.size.x;
            currentPiece = 1;
            // Foreground layers sit at z = -1, in front of background layers at z = 0, and Update
            // rewrites every piece's z to this value each frame.
            currentZ = isForeGround ? -1 : 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (layerPieces.Length > 0)
        {
            foreach (GameObject layerPiece in layerPieces)
            {
                layerPiece.transform.position = new Vector3(layerPiece.transform.position.x - Time.deltaTime * speed, layerPiece.transform.position.y, currentZ);
            }
            if (layerPieces[currentPiece].transform.position.x <= -5)
            {
                // With three pieces and currentPiece 1, spent is 0 and rightmost is -1, wrapped to
                // 2, so piece 0 jumps to one width right of piece 2 and currentPiece becomes 2.
                int spentPiece = currentPiece - 1;
                int rightmostPiece = currentPiece - 2;
                if (spentPiece < 0)
                {
                    spentPiece += layerPieces.Length;
                }
                if (rightmostPiece < 0)
                {
                    rightmostPiece += layerPieces.Length;
                }
                layerPieces[spentPiece].transform.position = layerPieces[rightmostPiece].transform.position + new Vector3(pieceWidth, 0, 0);
                currentPiece++;
                if (currentPiece >= layerPieces.Length)
                {
                    currentPiece -= layerPieces.Length;
                }
            }
        }
    }
}
