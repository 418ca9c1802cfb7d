public delegate void Invokable();
