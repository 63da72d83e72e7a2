/*
 * Holds a vertical list of fixed-size rows and draws them with alternating background colors.
 * Headings and stat lines go in Labels, and numbered score entries go in Rows. Draw lays out all
 * labels first, then all rows, one RowHeight apart and starting RowOffset rows down. CountRows
 * reports the same total so callers can size scrolling from it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class TextPanel
{
	public List<PanelLabel> Rows;
	public List<RowLabel> Labels;

	Texture2D image;
	/// <summary>
	/// The number of empty row slots left before the first drawn entry. It is counted by CountRows
	/// and used as the starting slot in Draw.
	/// </summary>
	public int RowOffset;

	public int RowWidth = 250;
	public int RowHeight = 32;
	public float Scale = 1f;

	public TextPanel( ContentManager content, float scale, int rowWidth, int rowHeight )
	{
		this.Scale = scale;
		image = Bootstrap.LoadContent<Texture2D>( content, "Sprites/textures/areasprite" );

		Labels = new List<RowLabel>();
		Rows = new List<PanelLabel>();

		this.RowWidth = rowWidth;
		this.RowHeight = rowHeight;
	}

	public int CountRows()
	{
		// Includes RowOffset so that reserved empty slots count toward the scroll range.
		return Labels.Count + Rows.Count + RowOffset;
	}

	public void AddRow( string rightLabel, string leftLabel, string rightSubLabel, SpriteFont font )
	{
		PanelLabel row = new PanelLabel( image, Scale );
		// Entries are numbered from Rows.Count + 1, independent of any labels, so the third added
		// row is prefixed "3.".
		row.SetText( rightLabel, ( Rows.Count + 1 ) + "." + leftLabel, rightSubLabel, font );
		Rows.Add( row );
	}

	public void AddCenteredLabel( string text, float margin, SpriteFont font, bool stack )
	{
		RowLabel label = new RowLabel( image, Scale );
		label.SetRightText( text, margin, font, true );
		Labels.Add( label );
	}

	public void AddHeading( string text, float margin, SpriteFont font )
	{
		RowLabel label = new RowLabel( image, Scale );
		label.SetLeftText( text, margin, font );
		Labels.Add( label );

		label.LeftTextColor = Color.Maroon;
	}

	public void AddStat( string leftText, string rightText, float leftMargin, float rightMargin, SpriteFont leftFont, SpriteFont rightFont )
	{
		RowLabel label = new RowLabel( image, Scale );
		label.SetTexts( leftText, rightText, leftMargin, rightMargin, leftFont, rightFont );
		Labels.Add( label );
		label.LeftTextColor = Color.Black;
		label.RightTextColor = new Color( 72, 94, 109 );
	}

	public void Draw( SpriteBatch spriteBatch, Vector2 position )
	{
		Color colorOne = new Color( 241, 234, 224, 255 );
		Color colorTwo = new Color( 235, 224, 206, 255 );

		// Slots count up from RowOffset. With RowOffset 1 and RowHeight 36, the first entry is
		// drawn 36 pixels below position.
		int count = RowOffset;

		if ( Labels != null ) {
			for ( int i = 0; i < Labels.Count; i++ ) {
				// Stripe colors follow each list's own index, and the count restarts at zero for
				// Rows. After an odd number of labels, the first row therefore repeats the last
				// label's color.
				if ( i % 2 == 0 ) {
					Labels[ i ].Draw( spriteBatch, colorOne,
					 new Rectangle( (int)position.X, (int)position.Y + ( RowHeight ) * ( count++ ),
					  RowWidth, RowHeight ) );
				} else {
					Labels[ i ].Draw( spriteBatch, colorTwo,
					 new Rectangle( (int)position.X, (int)position.Y + ( RowHeight ) * ( count++ ), RowWidth,
					  RowHeight ) );
				}
			}
		}
		if ( Rows != null ) {
			for ( int i = 0; i < Rows.Count; i++ ) {
				if ( i % 2 == 0 ) {
					Rows[ i ].Draw( spriteBatch, colorOne,
					 new Rectangle( (int)position.X, (int)position.Y + ( RowHeight ) * ( count++ ),
					  RowWidth, RowHeight ) );
				} else {
					Rows[ i ].Draw( spriteBatch, colorTwo,
					 new Rectangle( (int)position.X, (int)position.Y + ( RowHeight ) * ( count++ ), RowWidth,
					  RowHeight ) );
				}
			}
		}
	}
}
