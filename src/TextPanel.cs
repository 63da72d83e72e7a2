using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class TextPanel
{
	public List<PanelLabel> Rows;
	public List<RowLabel> Labels;

	Texture2D image;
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
		return Labels.Count + Rows.Count + RowOffset;
	}

	public void AddRow( string one, string two, string three, SpriteFont font )
	{
		PanelLabel qli = new PanelLabel( image, Scale );
		qli.SetText( one, ( Rows.Count + 1 ) + "." + two, three, font );
		Rows.Add( qli );
	}

	public void AddCenteredLabel( string input, float model, SpriteFont font, bool stack )
	{
		RowLabel qli = new RowLabel( image, Scale );
		qli.SetRightText( input, model, font, true );
		Labels.Add( qli );
	}

	public void AddHeading( string input, float model, SpriteFont font )
	{
		RowLabel qli = new RowLabel( image, Scale );
		qli.SetLeftText( input, model, font );
		Labels.Add( qli );

		qli.LeftTextColor = Color.Maroon;
	}

	public void AddStat( string input, string two, float model, float model2, SpriteFont font, SpriteFont mII )
	{
		RowLabel qli = new RowLabel( image, Scale );
		qli.SetTexts( input, two, model, model2, font, mII );
		Labels.Add( qli );
		qli.LeftTextColor = Color.Black;
		qli.RightTextColor = new Color( 72, 94, 109 );
	}

	public void Draw( SpriteBatch spriteBatch, Vector2 position )
	{
		Color colorOne = new Color( 241, 234, 224, 255 );
		Color colorTwo = new Color( 235, 224, 206, 255 );

		int count = RowOffset;

		if ( Labels != null ) {
			for ( int i = 0; i < Labels.Count; i++ ) {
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
