/*
 * Scrolls a list of role titles and names up the screen, then loads the next scene. Start builds
 * the entries and records the start time. OnGUI then runs each frame: it lets Cancel end the
 * credits early, rebuilds the entries when the screen changes, and draws them. Each entry's
 * vertical position is worked out from elapsed time and the heights of the entries above it.
 * Because no position is stored between frames, rebuilding the entries never loses scroll
 * progress.
 */
using UnityEngine;

public class Credits : Script {
    public string nextScene = "MainMenu";

    public Rect titleRect = new Rect(5, 0, 95, 8);                       // In percent of screen size
    public GUIStyle creditsTitleStyle;
    public Rect nameRect = new Rect(10, 0, 90, 6);                       // In percent of screen size
    public GUIStyle creditsNameStyle;

    /// <summary>
    /// Scroll speed is in percent of screen height per second; the spacing is an extra gap in
    /// percent added for each entry index.
    /// </summary>
    public float creditSpeed = 10;
    public float creditsSpacing = 2;

	private float creditStartTime;
	private CreditsEntry[] creditEntries;

	void Start()
	{
        GenerateCredits();
		creditStartTime = Time.time;
	}

    void OnGUI()
	{
        // Cancel skips the rest of the credits and loads the next scene at once.
        if (Input.GetButtonDown("Cancel")) {
			EndCredits();
		}

		GUIScaleUtility.Update();
		if(GUIScaleUtility.ScreenChanged)
            GenerateCredits();
		
		DrawCredits();
	}

    private void EndCredits()
	{
        Application.LoadLevel(nextScene);
	}
	
	private void DrawCredits()
	{
        // Debug builds rebuild every frame, so edits to the rects and styles show while running.
        if (Debug.isDebugBuild)
            GenerateCredits();

		float totalHeight = 0;
		for(int i = 0; i < creditEntries.Length; i++)
		{
			// Everything is in percent of the screen, and 110 starts entries just below the bottom
			// edge. For example, the third entry (i = 2) follows a title of height 8 and a name of
			// height 6, so totalHeight is 14 and spacing 2 gives 110 + 14 + 4 = 128 at start.
			// After 5 s at speed 10 it sits at 78.
			float top = 110 + totalHeight + i*creditsSpacing - (Time.time - creditStartTime)*creditSpeed;
			creditEntries[i].DrawAt(top);
			
			totalHeight += creditEntries[i].Position.height;
		}

		// Only the last entry is checked because it is the lowest and leaves the screen last.
		// IsDone is set inside DrawAt, so this check must follow the loop.
		if(creditEntries[creditEntries.Length - 1].IsDone)
			EndCredits();
	}

    private void GenerateCredits()
    {
        // Titles share titleRect and names share nameRect. Only x, width and height are used; the
        // y of 0 is replaced by the top computed when drawing.
        creditEntries = new [] {
		    new CreditsEntry("Game Director", titleRect)
			{ Style = creditsTitleStyle },
			new CreditsEntry("Oliver Grant Hale", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Game Designer", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Peter Lowell", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Level Designer", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Simon Archer", nameRect)
            { Style = creditsNameStyle },
			
            new CreditsEntry("Lead Programmer", titleRect)
			{ Style = creditsTitleStyle },
			new CreditsEntry("Martin Cole Brennan", nameRect)
			{ Style = creditsNameStyle },

            new CreditsEntry("Programmers", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Lucas Fairley", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Victor Ames", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Felix Noel Harper", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Hugo Whitman", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Oscar Reed-Lambert", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Ethan Moss Calder", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Art Director", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Clara Louise Finch-Warren", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Animators", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Nora Belle Sutton", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Anna-Lise Carver", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("CG Artists", titleRect)
			{ Style = creditsTitleStyle },
			new CreditsEntry("Paul Dorsey", nameRect)
			{ Style = creditsNameStyle },
			new CreditsEntry("Leo Barnes", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Audio Designer and Composer", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Adrian Holt", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Project Manager", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Ralph Monroe", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Voice Acting", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Ivan Stone-Webber", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Voice Recording", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Gavin Thorpe", nameRect)
			{ Style = creditsNameStyle },
			
            new CreditsEntry("Voice Editing", titleRect)
			{ Style = creditsTitleStyle },
            new CreditsEntry("Julian Marsh", nameRect)
            { Style = creditsNameStyle }
        };
    }

	/// <summary>
	/// One scrolling line holding text and/or a texture. Its horizontal placement and size come
	/// from Position, and its vertical placement comes from the caller.
	/// </summary>
	private class CreditsEntry
	{
		public CreditsEntry(string text, Rect position) : this(position)
		{
			Text = text;
		}
		
		public CreditsEntry(Texture texture, Rect position) : this(position)
		{
			Texture = texture;
		}
		
		/// <summary>
		/// Shared by both public constructors so every property starts unset and IsDone starts
		/// false.
		/// </summary>
		private CreditsEntry(Rect position)
		{
			Position = position;
			Texture = null;
			Text = null;
			Style = null;
			IsDone = false;
		}
		
		public Rect Position { get; private set; }
		
		public GUIStyle Style { get; set; }
		
		private Texture Texture { get; set; }
		
		private string Text { get; set; }

		public bool IsDone { get; private set; }
		
		public void DrawAt(float top)
		{
			Rect rect = GUIScaleUtility.GetRectFromPercentage(Position.xMin, top, Position.width, Position.height);
			
			if(Texture != null)
			{
				GUI.DrawTexture(rect, Texture);
			}
			
			if(Text != null)
			{
				GUI.Label(rect, Text, Style);
			}

			// Done once the bottom edge reaches the screen top; a title of height 8 is done when
			// top is -8 or less.
			if(top + Position.height <= 0)
			{
				IsDone = true;
			}
		}
	}

}
