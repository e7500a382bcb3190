using UnityEngine;
using UnityEngine.UI;

public class FogOfWar : MonoBehaviour
{
    public Texture2D fogTexture;  // Текстура тумана
    
    public RawImage fogImage;     // Изображение для отображения тумана
    public float revealRadius = 5f; // Радиус видимости

    private Color32[] fogPixels; // Массив пикселей текстуры тумана
    private int textureWidth, textureHeight;

    void Start()
    {
        // The texture must be readable for GetPixels32 and SetPixels32 to work.
        textureWidth = fogTexture.width;
        textureHeight = fogTexture.height;

        fogPixels = fogTexture.GetPixels32();

        // Заполняем текстуру черным цветом (непрозрачный туман)
        for (int i = 0; i < fogPixels.Length; i++)
        {
            // Fog starts fully opaque black regardless of the texture's original contents.
            fogPixels[i] = new Color32(0, 0, 0, 255);
        }

        UpdateFogTexture();
    }

    void Update()
    {
        RevealArea(transform.position, revealRadius);
    }

    void RevealArea(Vector3 worldPos, float radius)
    {
        // World position is divided by texture size, then multiplied back below, so one world unit
        // maps to one pixel.
        Vector2 texCoord = new Vector2(worldPos.x / textureWidth, worldPos.y / textureHeight);

        // The half-size of the cleared square is the radius in pixels, e.g. 5 gives 5 pixels each way.
        int pixelRadius = Mathf.RoundToInt(radius);

        for (int x = -pixelRadius; x <= pixelRadius; x++)
        {
            for (int y = -pixelRadius; y <= pixelRadius; y++)
            {
                int px = Mathf.RoundToInt(texCoord.x * textureWidth) + x;
                int py = Mathf.RoundToInt(texCoord.y * textureHeight) + y;

                // Pixels outside the texture are skipped, so revealing near an edge is harmless.
                if (px >= 0 && px < textureWidth && py >= 0 && py < textureHeight)
                {
                    int pixelIndex = py * textureWidth + px;
                    fogPixels[pixelIndex] = new Color32(0, 0, 0, 0); // Делаем прозрачным
                }
            }
        }

        // The full texture is re-uploaded every frame.
        UpdateFogTexture();
    }

    void UpdateFogTexture()
    {
        fogTexture.SetPixels32(fogPixels);
        fogTexture.Apply();
        fogImage.texture = fogTexture;
    }
}
