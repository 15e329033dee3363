namespace TORBEBEX.Core { }
