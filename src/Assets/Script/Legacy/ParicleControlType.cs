// How ParticleController shows a ParticleControl's particles.
public enum ParicleControlType { None, HideRun, RunHide }
