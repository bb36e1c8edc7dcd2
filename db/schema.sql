-- Cargarlo de nuevo conserva los datos.
CREATE TABLE IF NOT EXISTS Instalaciones (
	Id INT UNSIGNED AUTO_INCREMENT PRIMARY KEY,
	IdProveedor INT UNSIGNED NOT NULL,
	Fecha DATE NOT NULL,
	Factura VARCHAR(30) NOT NULL,
	PorcentajeImpuesto DECIMAL(5,2) NOT NULL,
	Impuesto DECIMAL(12,2) NOT NULL,
	Importe DECIMAL(12,2) NOT NULL,
	CveStatus CHAR(1) NOT NULL DEFAULT 'A',
	ModificadoPor INT UNSIGNED NOT NULL
);

CREATE TABLE IF NOT EXISTS InstalacionesDeta (
	Id INT UNSIGNED AUTO_INCREMENT PRIMARY KEY,
	IdInstalacion INT UNSIGNED NOT NULL,
	IdVenta INT UNSIGNED NOT NULL,
	IdArticulo INT UNSIGNED NOT NULL,
	Cantidad INT UNSIGNED NOT NULL,
	Unitario DECIMAL(12,2) NOT NULL,
	Impuesto DECIMAL(12,2) NOT NULL,
	Importe DECIMAL(12,2) NOT NULL,
	CveStatus CHAR(1) NOT NULL DEFAULT 'A',
	ModificadoPor INT UNSIGNED NOT NULL,
	KEY ( IdVenta, IdArticulo )
);

-- Las líneas de venta son de la parte de ventas del programa.
CREATE TABLE IF NOT EXISTS VentasDeta (
	IdVenta INT UNSIGNED NOT NULL,
	IdArticulo INT UNSIGNED NOT NULL,
	Descripcion VARCHAR(100) NOT NULL,
	Cantidad INT UNSIGNED NOT NULL,
	PRIMARY KEY ( IdVenta, IdArticulo )
);

CREATE TABLE IF NOT EXISTS Privilegios (
	IdEmpleado INT UNSIGNED NOT NULL,
	Permiso VARCHAR(50) NOT NULL,
	PRIMARY KEY ( IdEmpleado, Permiso )
);

DELIMITER //

CREATE OR REPLACE PROCEDURE Instalaciones_ObtenerPorId( P_Id INT UNSIGNED )
	SELECT * FROM Instalaciones WHERE Id = P_Id //

CREATE OR REPLACE PROCEDURE Instalaciones_Obtener( P_FechaInicial DATE, P_FechaFinal DATE, P_IdProveedor INT UNSIGNED,
	P_CveStatus VARCHAR(10), P_Usuario INT UNSIGNED, P_Pagina INT UNSIGNED, P_Registros INT UNSIGNED )
BEGIN
	DECLARE filas BIGINT UNSIGNED DEFAULT IF( P_Registros = 0, 18446744073709551615, P_Registros );
	DECLARE salto BIGINT UNSIGNED DEFAULT P_Pagina * P_Registros;
	SELECT * FROM Instalaciones
	WHERE Fecha BETWEEN P_FechaInicial AND P_FechaFinal
		AND ( P_IdProveedor = 0 OR IdProveedor = P_IdProveedor )
		AND LOCATE( CveStatus, P_CveStatus ) > 0
	ORDER BY Fecha, Id
	LIMIT salto, filas;
END //

CREATE OR REPLACE PROCEDURE Instalaciones_ObtenerPorFactura( P_IdProveedor INT UNSIGNED, P_Factura VARCHAR(30) )
	SELECT * FROM Instalaciones WHERE IdProveedor = P_IdProveedor AND Factura = P_Factura ORDER BY Id //

CREATE OR REPLACE PROCEDURE Instalaciones_Guardar( INOUT P_Id INT UNSIGNED, P_IdProveedor INT UNSIGNED, P_Fecha DATE,
	P_Factura VARCHAR(30), P_PctImpuesto DECIMAL(5,2), P_Impuesto DECIMAL(12,2), P_Importe DECIMAL(12,2), P_Usuario INT UNSIGNED )
IF P_Id = 0 THEN
	INSERT INTO Instalaciones( IdProveedor, Fecha, Factura, PorcentajeImpuesto, Impuesto, Importe, ModificadoPor )
	VALUES( P_IdProveedor, P_Fecha, P_Factura, P_PctImpuesto, P_Impuesto, P_Importe, P_Usuario );
	SET P_Id = LAST_INSERT_ID();
ELSE
	UPDATE Instalaciones SET IdProveedor = P_IdProveedor, Fecha = P_Fecha, Factura = P_Factura, PorcentajeImpuesto = P_PctImpuesto,
		Impuesto = P_Impuesto, Importe = P_Importe, ModificadoPor = P_Usuario
	WHERE Id = P_Id;
END IF //

CREATE OR REPLACE PROCEDURE Instalaciones_Cancelar( P_Id INT UNSIGNED, P_Usuario INT UNSIGNED )
	UPDATE Instalaciones SET CveStatus = 'C', ModificadoPor = P_Usuario WHERE Id = P_Id //

CREATE OR REPLACE PROCEDURE Instalaciones_ObtenerDesgloseDetalles( P_IdInstalacion INT UNSIGNED )
	SELECT d.IdVenta, d.IdArticulo, v.Descripcion, d.Cantidad, d.Unitario, d.Impuesto, d.Importe
	FROM InstalacionesDeta d LEFT JOIN VentasDeta v ON v.IdVenta = d.IdVenta AND v.IdArticulo = d.IdArticulo
	WHERE d.IdInstalacion = P_IdInstalacion AND d.CveStatus = 'A'
	ORDER BY d.Id //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_ObtenerPorId( P_Id INT UNSIGNED )
	SELECT * FROM InstalacionesDeta WHERE Id = P_Id //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_Obtener( P_IdInstalacion INT UNSIGNED )
	SELECT * FROM InstalacionesDeta WHERE IdInstalacion = P_IdInstalacion ORDER BY Id //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_ObtenerPorVenta( P_IdVenta INT UNSIGNED )
	SELECT * FROM InstalacionesDeta WHERE IdVenta = P_IdVenta ORDER BY Id //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_ObtenerNumArticulosInstalables( P_IdVenta INT UNSIGNED, P_IdArticulo INT UNSIGNED )
	SELECT GREATEST( 0,
		COALESCE( ( SELECT SUM( Cantidad ) FROM VentasDeta WHERE IdVenta = P_IdVenta AND IdArticulo = P_IdArticulo ), 0 )
		- COALESCE( ( SELECT SUM( d.Cantidad ) FROM InstalacionesDeta d JOIN Instalaciones i ON i.Id = d.IdInstalacion
			WHERE d.IdVenta = P_IdVenta AND d.IdArticulo = P_IdArticulo AND d.CveStatus = 'A' AND i.CveStatus = 'A' ), 0 ) ) //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_Guardar( INOUT P_Id INT UNSIGNED, P_IdInstalacion INT UNSIGNED, P_IdVenta INT UNSIGNED,
	P_IdArticulo INT UNSIGNED, P_Cantidad INT UNSIGNED, P_Unitario DECIMAL(12,2), P_Impuesto DECIMAL(12,2), P_Importe DECIMAL(12,2),
	P_CveStatus CHAR(1), P_Usuario INT UNSIGNED )
IF P_Id = 0 THEN
	INSERT INTO InstalacionesDeta( IdInstalacion, IdVenta, IdArticulo, Cantidad, Unitario, Impuesto, Importe, ModificadoPor )
	VALUES( P_IdInstalacion, P_IdVenta, P_IdArticulo, P_Cantidad, P_Unitario, P_Impuesto, P_Importe, P_Usuario );
	SET P_Id = LAST_INSERT_ID();
ELSE
	UPDATE InstalacionesDeta SET IdInstalacion = P_IdInstalacion, IdVenta = P_IdVenta, IdArticulo = P_IdArticulo, Cantidad = P_Cantidad,
		Unitario = P_Unitario, Impuesto = P_Impuesto, Importe = P_Importe, CveStatus = P_CveStatus, ModificadoPor = P_Usuario
	WHERE Id = P_Id;
END IF //

CREATE OR REPLACE PROCEDURE InstalacionesDeta_Cancelar( P_Id INT UNSIGNED, P_Usuario INT UNSIGNED )
	UPDATE InstalacionesDeta SET CveStatus = 'C', ModificadoPor = P_Usuario WHERE Id = P_Id //

CREATE OR REPLACE PROCEDURE VentasDeta_ObtenerPorArticulo( P_IdVenta INT UNSIGNED, P_IdArticulo INT UNSIGNED )
	SELECT * FROM VentasDeta WHERE IdVenta = P_IdVenta AND IdArticulo = P_IdArticulo //

CREATE OR REPLACE PROCEDURE Privilegios_Validar( P_IdEmpleado INT UNSIGNED, P_Permiso VARCHAR(50) )
	SELECT COUNT(*) FROM Privilegios WHERE IdEmpleado = P_IdEmpleado AND Permiso = P_Permiso //

DELIMITER ;
