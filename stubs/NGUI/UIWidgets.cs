// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIAtlas):
// NGUI is not here and nothing is drawn, so a widget only keeps the values the game sets and reads.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[SerializeField] float m_fAlpha = 1f;

	public virtual float alpha
	{
		get { return m_fAlpha; }
		set { m_fAlpha = value; }
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	// A widget's alpha is its colour's alpha.
	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
}
