/*
 * Resolves collisions between chess figures from opposing sides with a rock-paper-scissors rule: a
 * tower beats a king, a king beats a horse, a horse beats a tower, and two figures of the same
 * type destroy each other. Only left-side figures react to collisions. The result is applied to
 * both figures through delayed Invoke calls that stop movement, play effects and finally pass each
 * loser to its Spawnable. A losing figure's collider is switched off at once, so it cannot collide
 * again before it respawns.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class ChessFigure : MonoBehaviour 
{
	public enum ChessType {Tower, King, Horse};
	public ChessType type;
	public Spawnable spawnable;
	public bool leftSide;
	public Animator figureAnimator;
	public Animator fallEffectAnimator;
	public Animator explodeEffectAnimator;
	public MovingObject movingObject;

	private Collider2D collider;

	[System.Serializable] public class CharacterEvent: UnityEvent{};
	
    [SerializeField]
    [FormerlySerializedAs("onKillOponnent")]
    protected CharacterEvent m_onKillOponnent = new CharacterEvent();

    public CharacterEvent onKillOponnent { get { return m_onKillOponnent; } set { m_onKillOponnent = value; } }

    [SerializeField]
    [FormerlySerializedAs("onKillBoth")]
    protected CharacterEvent m_onKillBoth = new CharacterEvent();

    public CharacterEvent onKillBoth { get { return m_onKillBoth; } set { m_onKillBoth = value; } }

    void Awake()
    {
		collider = GetComponent<Collider2D> ();
    }

	public void FigureCollision(ChessFigure figure)
	{
		if (type == ChessType.Tower)
		{
			switch (figure.type)
			{
				case ChessType.Tower:
					KillBoth (figure);
				break;
				case ChessType.King:
					KillOponent (figure);
				break;
				case ChessType.Horse:
					KillMe (figure);
				break;
			}
		}
		else if (type == ChessType.King)
		{
			switch (figure.type)
			{
				case ChessType.Tower:
					KillMe (figure);
				break;
				case ChessType.King:
					KillBoth (figure);
				break;
				case ChessType.Horse:
					KillOponent (figure);
				break;
			}
		}
		else if (type == ChessType.Horse)
		{
			switch (figure.type)
			{
				case ChessType.Tower:
					KillOponent (figure);
				break;
				case ChessType.King:
					KillMe (figure);
				break;
				case ChessType.Horse:
					KillBoth (figure);
				break;
			}
		}
	}

	/// <summary>
	/// Only left-side figures run this, so a collision between a left and a right figure is
	/// resolved once, from the left figure's side.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (!leftSide)
		{
			return;
		}

		ChessFigure figure = collision.collider.GetComponent<ChessFigure>();

		if (figure == null)
		{
			return;
		}

		FigureCollision (figure);

		return;
	}


	/// <summary>
	/// The collider goes off immediately, movement stops after 0.2 s, the fall effect plays at 0.5
	/// s and RespawnMe runs at 1.5 s. The winner's onKillOponnent fires here as it does in
	/// KillOponent. Invoke finds methods by name, so renaming these private methods silently stops
	/// them from being called.
	/// </summary>
	private void KillMe(ChessFigure figure)
	{
		Invoke ("RespawnMe", 1.5f);
		figure.figureAnimator.SetTrigger ("Kill");
		figureAnimator.SetTrigger ("Death");
		Invoke ("StopMovement", 0.2f);
		collider.enabled = false;
		Invoke ("FallEffect", 0.5f);
		figure.onKillOponnent.Invoke ();
		return;
	}

	private void KillOponent(ChessFigure figure)
	{
		figure.Invoke ("RespawnMe", 1.5f);
		figureAnimator.SetTrigger ("Kill");
		figure.figureAnimator.SetTrigger ("Death");
		figure.Invoke ("StopMovement", 0.2f);
		figure.collider.enabled = false;
		figure.Invoke ("FallEffect", 0.5f);
		m_onKillOponnent.Invoke ();
		return;
	}

	/// <summary>
	/// Both figures respawn after 2 s and stop after 0.5 s. Only this figure's explosion effect
	/// plays, and only its onKillBoth fires.
	/// </summary>
	private void KillBoth(ChessFigure figure)
	{
		figure.Invoke ("RespawnMe", 2f);
		figure.figureAnimator.SetTrigger ("BothDeath");
		figure.collider.enabled = false;
		figure.Invoke ("StopMovement", 0.5f);
		Invoke ("RespawnMe", 2f);
		figureAnimator.SetTrigger ("BothDeath");
		collider.enabled = false;
		Invoke ("StopMovement", 0.5f);
		Invoke ("ExplodeEffect", 0.2f);
		m_onKillBoth.Invoke ();
		return;
	}

	private void ExplodeEffect()
	{
		explodeEffectAnimator.SetTrigger ("explode");
	}

	private void FallEffect()
	{
		fallEffectAnimator.SetTrigger ("effect");
	}

	private void StopMovement()
	{
		movingObject.DeactivateMovement ();
	}

	/// <summary>
	/// The collider is switched back on after Spawnable.Destroy, so the figure can collide again if
	/// it is reused.
	/// </summary>
	private void RespawnMe()
	{
		spawnable.Destroy ();
		collider.enabled = true;
	}
}
