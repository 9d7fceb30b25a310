// Stand-in for the "Advanced C# Messenger" event bus: the listener delegate types, with no argument, one or two.
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
