namespace Sollemex.GdsChannels.Scenes.Models
{
  using System;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;

  /// <summary>
  /// Represents a single entry in a scene defintion. It consits of a datapoint and the value which should be set
  /// when calling the scene.
  /// </summary>
  public class SceneEntryModel
  {
    /// <summary>
    /// New entries are active and take part in learning in by default.
    /// </summary>
    private bool isActive = true;

    private bool learnIn = true;

    /// <summary>
    /// A zero delay means the value is set as soon as the scene is called.
    /// </summary>
    private TimeSpan delay = TimeSpan.FromSeconds(0);

    /// <summary>
    /// Gets or sets the data point targeted by this scene entry..
    /// </summary>
    public IDataPointModel DataPoint { get; set; }

    /// <summary>
    /// Gets or sets the value which should be set when running the configured scene. 
    /// Must match the target datapoint's type.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the delay in seconds.
    /// </summary>
    public TimeSpan Delay
    {
      get
      {
        return this.delay;
      }

      set
      {
        this.delay = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the scene entry is active when the scene is called.
    /// </summary>
    public bool IsActive
    {
      get
      {
        return this.isActive;
      }

      set
      {
        this.isActive = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the scene entry should do nothing when the scene is learned in.
    /// </summary>
    public bool LearnIn
    {
      get
      {
        return this.learnIn;
      }

      set
      {
        this.learnIn = value;
      }
    }
  }
}
