// The centring steps of ScrollCenterUI's scroll list (ShopUI.cs).
public enum CenterState { NONE, FIND, MOVE, END }
